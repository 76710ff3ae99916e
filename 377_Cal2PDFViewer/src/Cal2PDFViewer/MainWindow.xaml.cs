using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.Wpf.Business;

namespace Cal2PDFViewer
{
    /// <summary>
    /// Shows a certificate or record file as PDF: an Office file is converted to the PDF beside it
    /// first, a PDF is shown as it is. The certificates or records the file was made from are kept
    /// with the window.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(string fileName)
            : this(fileName, Enumerable.Empty<object>(), true, false)
        {
        }

        public MainWindow(string fileName, IEnumerable<Certificate> certificates, bool isPreview, bool isTempCert)
            : this(fileName, certificates.Cast<object>(), isPreview, isTempCert)
        {
        }

        public MainWindow(string fileName, IEnumerable<CalibrationRecord> records)
            : this(fileName, records.Cast<object>(), true, false)
        {
        }

        public MainWindow(string fileName, IEnumerable<UncertaintyEvaluationRecord> records)
            : this(fileName, records.Cast<object>(), true, false)
        {
        }

        private MainWindow(string fileName, IEnumerable<object> sources, bool isPreview, bool isTempCert)
        {
            InitializeComponent();
            FileName = fileName;
            Sources = sources == null ? new List<object>() : sources.ToList();
            IsPreview = isPreview;
            IsTempCert = isTempCert;
            Title = Path.GetFileName(fileName);
            Loaded += (s, e) => ShowFile();
        }

        /// <summary>
        /// The file shown.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// The certificates or records the file was made from.
        /// </summary>
        public IList<object> Sources { get; private set; }

        /// <summary>
        /// Whether the file is only previewed (not yet issued).
        /// </summary>
        public bool IsPreview { get; private set; }

        /// <summary>
        /// Whether the file is a temporary certificate.
        /// </summary>
        public bool IsTempCert { get; private set; }

        private void ShowFile()
        {
            string pdfFile = FileName;
            if (!string.Equals(Path.GetExtension(FileName), ".pdf", StringComparison.OrdinalIgnoreCase))
            {
                pdfFile = Path.ChangeExtension(FileName, ".pdf");
                if (!OfficeHelper.ConvertToPDF(FileName, ref pdfFile))
                {
                    return;
                }
            }
            if (File.Exists(pdfFile))
            {
                browser.Navigate(new Uri(Path.GetFullPath(pdfFile)));
            }
        }
    }
}
