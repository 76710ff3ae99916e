// Stand-in for the load and save options of Aspose.Cells (paid, not served here).
using System.Collections.Generic;
using System.Text;

namespace Aspose.Cells
{
    /// <summary>
    /// File formats of a workbook.
    /// </summary>
    public enum FileFormatType
    {
        Excel97To2003 = 5,
        Xlsx = 6,
    }

    /// <summary>
    /// Formats to save to.
    /// </summary>
    public enum SaveFormat
    {
        CSV = 1,
        Xlsx = 6,
        Excel97To2003 = 5,
        Pdf = 13,
    }

    /// <summary>
    /// Memory use while loading.
    /// </summary>
    public enum MemorySetting
    {
        Normal = 0,
        MemoryPreference = 1,
    }

    /// <summary>
    /// How text values are quoted in CSV.
    /// </summary>
    public enum TxtValueQuoteType
    {
        Normal = 0,
        Always = 1,
        Never = 2,
    }

    /// <summary>
    /// Load options.
    /// </summary>
    public class LoadOptions
    {
        /// <summary>
        /// Memory use while loading (NPOI loads the whole file either way).
        /// </summary>
        public MemorySetting MemorySetting { get; set; }
    }

    /// <summary>
    /// Base of the save options.
    /// </summary>
    public abstract class SaveOptions
    {
        /// <summary>
        /// The format to save to.
        /// </summary>
        public SaveFormat SaveFormat { get; protected set; }
    }

    /// <summary>
    /// Options of a PDF save.
    /// </summary>
    public class PdfSaveOptions : SaveOptions
    {
        /// <summary>
        /// Initializes PDF options.
        /// </summary>
        public PdfSaveOptions()
        {
            SaveFormat = SaveFormat.Pdf;
        }

        /// <summary>
        /// The PDF standard to comply with.
        /// </summary>
        public Rendering.PdfCompliance Compliance { get; set; }

        /// <summary>
        /// Whether fonts are substituted character by character.
        /// </summary>
        public bool IsFontSubstitutionCharGranularity { get; set; }
    }

    /// <summary>
    /// Options of a text (CSV) save.
    /// </summary>
    public class TxtSaveOptions : SaveOptions
    {
        /// <summary>
        /// Initializes text options for the format.
        /// </summary>
        public TxtSaveOptions(SaveFormat saveFormat)
        {
            SaveFormat = saveFormat;
        }

        /// <summary>
        /// The text encoding (UTF-8 when not set).
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        /// <summary>
        /// How values are quoted.
        /// </summary>
        public TxtValueQuoteType QuoteType { get; set; }

        /// <summary>
        /// The separator of values.
        /// </summary>
        public char Separator { get; set; } = ',';
    }

    /// <summary>
    /// Font folders of the PDF renderer.
    /// </summary>
    public static class FontConfigs
    {
        private static readonly List<string> _fontFolders = new List<string>();

        /// <summary>
        /// Sets the folders fonts are looked up in.
        /// </summary>
        public static void SetFontFolders(string[] fontFolders, bool recursive)
        {
            lock (_fontFolders)
            {
                _fontFolders.Clear();
                _fontFolders.AddRange(fontFolders);
            }
        }
    }
}

namespace Aspose.Cells.Rendering
{
    /// <summary>
    /// PDF standards.
    /// </summary>
    public enum PdfCompliance
    {
        None = 0,
        Pdf14 = 1,
        PdfA1b = 2,
    }
}
