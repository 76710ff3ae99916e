/*
 * Defines a fixed set of save formats as static instances that register themselves in a shared
 * list during type initialization. Parse searches that list to map a file extension back to a
 * format, and ToString builds a display label from localized text.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.Wpf.Business.Enums
{
    public class SaveFormatType
    {
        private static readonly string _File = LanguageHelper.Instance.GetString("LANG_COMMON_FILEFORMAT_FILES");
        /// <summary>
        /// Must stay declared above the format instances: static initializers run in textual order,
        /// and the constructor adds to this list, so moving it below them would leave it null.
        /// </summary>
        private static readonly List<SaveFormatType> _SaveFormatTypeList = new List<SaveFormatType>();

        public static readonly SaveFormatType Excel =
            new SaveFormatType(
                15,
                ".xls;.xlsx", "*.xls;*.xlsx",
                LanguageHelper.Instance.GetString("LANG_COMMON_FILEFORMAT_EXCEL"));
        public static readonly SaveFormatType XLS = 
            new SaveFormatType(
                1, 
                ".xls", "*.xls", 
                LanguageHelper.Instance.GetString("LANG_COMMON_FILEFORMAT_XLS"));
        public static readonly SaveFormatType XLSX =
            new SaveFormatType(
                2,
                ".xlsx", "*.xlsx",
                LanguageHelper.Instance.GetString("LANG_COMMON_FILEFORMAT_XLSX"));
        public static readonly SaveFormatType PDF = 
            new SaveFormatType(
                268435456, 
                ".pdf", "*.pdf", 
                LanguageHelper.Instance.GetString("LANG_COMMON_FILEFORMAT_PDF"));

        public static SaveFormatType Parse(string extension)
        {
            // Stays null for a null input or an extension no format lists.
            SaveFormatType result = null;
            if (extension != null)
            {
                // Removes every leading dot and lowercases, so "XLSX", ".xlsx" and "..xlsx" all
                // become ".xlsx".
                var innerExtension = "." + extension.TrimStart('.').ToLower();
                result = _SaveFormatTypeList.FirstOrDefault(t => t.Extension == innerExtension);
                // The fallback checks each semicolon-separated entry. The earliest registered
                // format wins.
                if (result == null) result = _SaveFormatTypeList.FirstOrDefault(t => t.Extension.Split(';').Contains(innerExtension));
            }
            return result;
        }

        private SaveFormatType(int id, string extension, string displayExtension, string description)
        {
            ID = id;
            Extension = extension;
            DisplayExtension = displayExtension;
            Description = description;
            // Registration order is the order Parse searches.
            _SaveFormatTypeList.Add(this);
        }

        public int ID { get; set; }

        public string Extension { get; set; }

        public string DisplayExtension { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            // Gives e.g. the PDF description, the localized "files" word, then "(*.pdf)".
            return string.Format("{0} {1}({2})", Description, _File, DisplayExtension);
        }
    }
}
